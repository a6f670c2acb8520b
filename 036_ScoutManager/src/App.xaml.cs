/*
 * Starts the WPF client. While the constructor is still running, a splash window is shown on its
 * own STA thread, and unhandled dispatcher exceptions are routed to ExceptionPolicy. OnStartup
 * creates the logger, the client exception policy and the security provider, passes them to a
 * ConsoleBootstrapper, and runs Init and then Start. Closing the main window stops the
 * bootstrapper.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.NLog;
using Scout.Security;
using Telerik.Windows.Controls;

namespace Scout.Manager
{
    public partial class App : Application
    {
        private SplashScreen screen;
        private readonly Thread thread;
        private ConsoleBootstrapper bootstrapper;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public App()
        {
            // ServicePointManager.SecurityProtocol applies to the whole process, so TLS 1.0, 1.1
            // and 1.2 are enabled here before any client connection is made.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

            // The splash window runs its own ShowDialog message loop on a separate STA thread, so
            // it stays responsive while the main thread is busy starting up. IsBackground lets the
            // process exit without waiting for that thread.
            thread = new Thread(ShowSplashScreen);
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();

            // MainWindow stays null until ConsoleBootstrapper.OnInit assigns the shell window.
            Application.Current.MainWindow = null;
            Application.Current.DispatcherUnhandledException += OnDispatcherUnhandledException;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // The exception is marked handled only when the policy returns normally. If the policy
            // itself throws, the application shuts down with exit code -1.
            try
            {
                ExceptionPolicy.Instance.HandleException(e.Exception);
                e.Handled = true;
            }
            catch (Exception)
            {
                Application.Current.Shutdown(-1);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            StyleManager.ApplicationTheme = new SummerTheme();

            NLogSystem logger = new NLogSystem();
            ScoutClientExceptionPolicy exp = new ScoutClientExceptionPolicy();
            SecurityProvider sp = new SecurityProvider();

            bootstrapper = new ConsoleBootstrapper(logger, StringTable.YLPM1s0aCa(310), exp, sp);
            bootstrapper.Init();

            // This subscription has to come after Init. MainWindow was set to null in the
            // constructor and only gets a window during the bootstrapper's initialisation.
            this.MainWindow.Closing += OnMainWindowClosing;
            bootstrapper.Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMainWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            bootstrapper.Stop();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowSplashScreen()
        {
            Screen = new SplashScreen()
            {
                WindowStyle = WindowStyle.None,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Topmost = true
            };

            Screen.ShowDialog();
        }

        public SplashScreen Screen
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return screen; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { screen = value; }
        }
    }
}
