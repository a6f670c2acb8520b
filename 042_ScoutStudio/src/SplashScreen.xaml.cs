/*
 * Shows a splash window with the running executable's version and an animated trail of dots. A
 * timer fires each second on a pool thread, and every update is marshalled onto the dispatcher
 * captured in the constructor. CloseWindow uses the same dispatcher, so it can be called from any
 * thread.
 */
using System.Timers;
using System.Windows;
using System.Windows.Threading;

using Scout.Infrastructure;

namespace Scout.Studio
{
    public partial class SplashScreen : Window
    {
        #region Fields

        private readonly Dispatcher _dispatcher;
        private readonly Timer _timer;

        #endregion

        #region Constructors

        public SplashScreen()
        {
            _dispatcher = Dispatcher.CurrentDispatcher;

            InitializeComponent();

            versionTxt.Text = VersionHelper.CurrentExeVersion.ToString();

            _timer = new Timer();
            _timer.Elapsed += TmrElapsed;
            _timer.Interval = 1000;
            _timer.Start();
        }

        #endregion

        #region Methods

        public void CloseWindow()
        {
            _dispatcher.Invoke(() =>
                {
                    // Stopping and unhooking the timer before Close keeps later ticks from
                    // touching a closed window.
                    _timer.Stop();
                    _timer.Elapsed -= TmrElapsed;
                    Close();
                });
        }

        private void TmrElapsed(object sender, ElapsedEventArgs e)
        {
            // Each tick steps the text through "", ".", "..", "..." and back to "", so the loop
            // repeats every four seconds.
            _dispatcher.Invoke(() =>
            {
                if (process.Text == "...")
                {
                    process.Text = "";
                }
                else
                    process.Text += ".";
            });
        }
        #endregion

         
    }
}
