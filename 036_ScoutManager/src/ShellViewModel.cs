/*
 * View model behind the main window. The constructor builds the navigation panel and the menu with
 * their models, and subscribes to ViewController and UI-culture changes. Each ViewController
 * property change either rebuilds the Status collection or copies the controller's MainView, and
 * raises a notification so bindings refresh. Title is computed on every read from localized
 * resources, the executable version and UserName.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Manager;
using Scout.Infrastructure.Client.Manager.Navigation;
using Scout.Manager.MainMenu;
using System.Windows.Controls;
using System.ComponentModel.Design;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Scout.Infrastructure.Authorization;
using Scout.Infrastructure.Client.Globalization;
using Scout.Manager.Navigation;
using Scout.Manager.Properties;

namespace Scout.Manager
{
    public class ShellViewModel : ViewModelBase
    {
        private NavigationView navigationPanel;
        private FrameworkElement mainView;
        private FrameworkElement mainMenu;
        private string userName;
        private ObservableCollection<StatusItem> statusItems;
        private MenuViewModel menuModel;

        public NavigationView NavigationPanel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return navigationPanel; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { navigationPanel = value; }
        }

        public FrameworkElement MainView
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mainView; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { mainView = value; }
        }

        public FrameworkElement MainMenu
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mainMenu; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { mainMenu = value; }
        }

        public string UserName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return userName; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                userName = value;
                // Raises two notifications. The second uses the same key that the UI-culture
                // handler raises, so bindings on that key refresh when either the name or the
                // culture changes.
                RaisePropertyChanged(StringTable.YLPM1s0aCa(202));
                RaisePropertyChanged(StringTable.YLPM1s0aCa(222));
            }
        }

        public ObservableCollection<StatusItem> Status
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return statusItems; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                statusItems = value;
                RaisePropertyChanged(StringTable.YLPM1s0aCa(236));
            }
        }

        public bool CanLogout
        {
            // Reads and writes go straight to menuModel, and this class raises no notification of
            // its own for CanLogout.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return menuModel.CanLogout; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { menuModel.CanLogout = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ShellViewModel()
        {
            NavigationView navView = new NavigationView();
            navView.Model = new NavigationViewModel(ViewController.Instance);
            NavigationPanel = navView;

            ViewController.Instance.PropertyChanged += OnViewControllerPropertyChanged;

            MenuView menuView = new MenuView();
            menuModel = new MenuViewModel();
            menuView.Model = menuModel;
            this.MainMenu = menuView;

            // A culture change re-raises the same key as a UserName change, so text built from
            // localized resources is read again.
            GlobalizationController.Instance.CurrentUiCultureChanged += (b, v) => RaisePropertyChanged(StringTable.YLPM1s0aCa(222));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnViewControllerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the key that Status itself raises rebuilds the list. Every other property name,
            // including null or empty, refreshes MainView.
            if (e.PropertyName == StringTable.YLPM1s0aCa(236))
            {
                var status = ViewController.Instance.Status;
                Status = StatusListToObservableCollection(status);
            }
            else
            {
                MainView = ViewController.Instance.MainView;
                // MainView's private setter raises nothing, so the notification is raised here
                // explicitly.
                RaisePropertyChanged(StringTable.YLPM1s0aCa(252));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private ObservableCollection<StatusItem> StatusListToObservableCollection(IReadOnlyCollection<string> status)
        {
            // A null list gives an empty collection rather than null, and null entries are
            // skipped. For example, ["a", null, "b"] becomes two StatusItems.
            if (status == null)
                return new ObservableCollection<StatusItem>();

            var result = new ObservableCollection<StatusItem>();
            foreach (var item in status)
            {
                if (item == null) continue;
                result.Add(new StatusItem(item));
            }
            return result;
        }

        public string Title
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The StringTable.YLPM1s0aCa(272) format receives the localized shell title, the
                // executable version and UserName as arguments 0, 1 and 2. A null UserName formats
                // as empty text.
                return string.Format(StringTable.YLPM1s0aCa(272), Scout.Manager.Properties.Resources.Shell_Title, VersionHelper.CurrentExeVersion, UserName);
            }
        }
    }
}
