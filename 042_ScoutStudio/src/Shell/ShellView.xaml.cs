/*
 * Exposes the shell's view model through DataContext and the docking host as the content of the
 * dock element. Once loaded outside the designer, it asks the running App to close its splash
 * screen.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Scout.Infrastructure.Client.Explorer.Docking;

namespace Scout.Studio.Shell {
  public partial class ShellView {

    public ShellViewModel Model {
      get { return DataContext as ShellViewModel; }
      set { DataContext = value; }
    }

    public IDockingHost DockingHost {
      get { return dock.Content as IDockingHost; }
      set { dock.Content = value; }
    }

    #region constructor

    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
    public ShellView() {
      InitializeComponent();
      Loaded += ShellLoaded;
    }

    #endregion

    #region eventhandler

    /// <summary>
    /// Nothing happens in design mode or when the current application is not App.
    /// </summary>
    private void ShellLoaded(object sender, RoutedEventArgs e) {
      if (!DesignerProperties.GetIsInDesignMode(this)) {
        var app = Application.Current as App;
        if (app != null) {
          app.CloseSplashScreen();
        }
      }
    }

    #endregion
  }
}
