/*
 * Sets process-wide state at startup: the allowed TLS versions, the ru-RU culture for threads and
 * localized resources, and a handler that absorbs dispatcher exceptions. A splash window runs on
 * its own STA thread while OnStartup applies the theme and drives the bootstrapper through Init,
 * then Start. Closing the main window calls Stop. CloseSplashScreen closes the splash and clears
 * the Screen property the splash thread set.
 */
using System;
using System.Net;
using System.Resources;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Globalization;
using Scout.Infrastructure.Client.Properties;
using Scout.NLog;
using Scout.Security;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Input;
using Windows7Theme = Telerik.Windows.Controls.Windows7Theme;
using Theme = Telerik.Windows.Controls.Theme;

namespace Scout.Studio
{
    public partial class App
    {
        /// <summary>
        /// Gets or sets the splashscreen window.
        /// </summary>
        private SplashScreen Screen { get; set; }

        private readonly Thread _th;
        private StudioBootstrapper _bootstrapper;

        public App()
        {
            // Sets the protocols that ServicePointManager-based connections may negotiate to TLS
            // 1.0, 1.1 and 1.2.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls |
                                                   SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

            var culture = new System.Globalization.CultureInfo("ru-RU");
            LocalizationManager.DefaultResourceManager = new ResourceManager(typeof(Russian));
            LocalizationManager.DefaultCulture = culture;

            Thread.CurrentThread.CurrentUICulture = culture;
            Thread.CurrentThread.CurrentCulture = culture;

            // The splash thread is given the culture explicitly, because a new thread does not
            // take the culture set on the current thread above. IsBackground keeps it from holding
            // the process open.
            _th = new Thread(ShowSplashScreen)
            {
                IsBackground = true,
                CurrentCulture = culture,
                CurrentUICulture = culture
            };
            // WPF windows need an STA thread, and ShowDialog then runs its own message loop there.
            _th.SetApartmentState(ApartmentState.STA);
            _th.Start();
            Current.MainWindow = null;
            Current.DispatcherUnhandledException += CurrentDispatcherUnhandledException;
        }

        /// <summary>
        /// Closes the splash screen.
        /// </summary>
        public void CloseSplashScreen()
        {
            if (Screen == null)
                return;

            Screen.CloseWindow();
            Screen = null;
        }

        /// <summary>
        /// Occurs when an exception is thrown by an application but not handled.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Threading.DispatcherUnhandledExceptionEventArgs"/> instance
        /// containing the event data. </param>
        private static void CurrentDispatcherUnhandledException(object sender,
                                                                DispatcherUnhandledExceptionEventArgs e)
        {
            // Marking the exception handled after the policy runs keeps the dispatcher running
            // instead of ending the application.
            ExceptionPolicy.Instance.HandleException(e.Exception);

            e.Handled = true;
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // Set before Init so that controls created afterwards use the Windows 7 theme.
            StyleManager.ApplicationTheme = new Windows7Theme();

            _bootstrapper = new StudioBootstrapper(false, new NLogSystem(), "Scout.Studio.log",
                                                   new ScoutClientExceptionPolicy(), new SecurityProvider());
            _bootstrapper.Init();
            // MainWindow was set to null in the constructor, so Init must have assigned it before
            // this line, or this subscription throws.
            MainWindow.Closing += MainWindowClosing;
            _bootstrapper.Start();
        }

        private void MainWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            _bootstrapper.Stop();
        }

        private void DateTimePickerLoaded(object sender, RoutedEventArgs e)
        {
            if (!(sender is RadDateTimePicker dtp))
            {
                return;
            }
            
            // A clone is used because the thread culture may be read-only, and changing it would
            // affect every consumer. ru-RU is the fallback when no culture is set.
            var culture = (Thread.CurrentThread.CurrentCulture?.Clone() as System.Globalization.CultureInfo) 
                          ?? new System.Globalization.CultureInfo("ru-RU");
            culture.DateTimeFormat.ShortTimePattern = "HH:mm";
            dtp.Culture = culture;
        }

        private void ShowSplashScreen()
        {
            // Runs on the splash thread, so the window belongs to that thread's dispatcher.
            // ShowDialog blocks the thread until the window closes.
            Screen = new SplashScreen {WindowStyle = WindowStyle.None, WindowStartupLocation = WindowStartupLocation.CenterScreen, Topmost = true};
            Screen.ShowDialog();
        }
    }
}
