using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Scout.Manager
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window 
    {
        #region Constructor

        public MainWindow()
        {
            InitializeComponent();
            Loaded += WindowHosting;
        }

        private void WindowHosting(object sender, RoutedEventArgs e)
        {
            // In the designer there is no running App instance to call into, so hosting is
            // skipped.
            if (DesignerProperties.GetIsInDesignMode(this)) return;
            var app = Application.Current as Scout.Manager.App;
            if (app != null) app.Screen.CloseWindow();
        }
        
        #endregion


        #region Model DP

        /// <summary>
        /// Gets or sets ShellViewModel (DataContext as ShellViewModel)
        /// </summary>
        public ShellViewModel Model
        {
            get { return DataContext as ShellViewModel; }
            set
            {
                DataContext = value;
                // Each non-null assignment adds another navigation pane, so setting Model twice
                // leaves two panes in the group.
                if (Model != null)
                {
                   
                    //initialize navigation host UI
                    var pane = new Telerik.Windows.Controls.RadPane { 
                        Content = Model.NavigationPanel,
                        CanUserClose = false
                    };

                    // The header text comes from a fresh ResourceProvider, so it follows that
                    // provider's Resources (the navigation title) rather than anything on the view model.
                    pane.SetBinding(Telerik.Windows.Controls.RadPane.HeaderProperty, new System.Windows.Data.Binding("Resources.Navigation_Title") { Source = new ResourceProvider() });
                    // This binding keeps the pane on the model's NavigationPanel when the model
                    // raises a change for it.
                    pane.SetBinding(Telerik.Windows.Controls.RadPane.ContentProperty, new System.Windows.Data.Binding("NavigationPanel") { Source = Model });

                    this._navigationHost.Items.Add(pane);
                    
                    //initialize main view host UI
                    this._documentHost.Content = Model.MainView;
                    // This binding replaces the direct assignment above, so the document host
                    // follows later changes to MainView.
                    this._documentHost.SetBinding(ContentControl.ContentProperty, new System.Windows.Data.Binding("MainView") { Source = Model });

                    //initialize main menu host UI
                    this._mainMenuHost.Content = Model.MainMenu;
                    
                }
            }
        }

        #endregion

    }
}
