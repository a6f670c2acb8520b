/*
 * Splash window that shows the assembly version and animates a progress text once a second. It
 * captures the dispatcher of the thread that creates it. Timer ticks and CloseWindow run their UI
 * work through that dispatcher with Invoke, because they may be called from other threads.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Timers;

namespace Scout.Manager
{
    public partial class SplashScreen : Window
    {
        private readonly Dispatcher dispatcher;
        private readonly Timer timer;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SplashScreen()
        {
            dispatcher = Dispatcher.CurrentDispatcher;
            InitializeComponent();
            versionTxt.Text = Assembly.GetExecutingAssembly().GetName().Version.ToString();

            timer = new Timer();
            timer.Elapsed += OnTimerElapsed;
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so OnTimerElapsed cannot
            // touch the controls directly.
            timer.Interval = 1000;
            timer.Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CloseWindow()
        {
            dispatcher.Invoke(new Action(CloseInternal));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnTimerElapsed(object sender, ElapsedEventArgs e)
        {
            dispatcher.Invoke(new Action(UpdateProcessText));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseInternal()
        {
            // The timer is stopped and unhooked before Close so that no later tick touches the
            // closed window.
            timer.Stop();
            timer.Elapsed -= OnTimerElapsed;
            this.Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateProcessText()
        {
            // Each tick appends the StringTable.YLPM1s0aCa(196) text until the whole text equals
            // StringTable.YLPM1s0aCa(186). The text then starts over from empty.
            if (process.Text == StringTable.YLPM1s0aCa(186))
                process.Text = "";
            else
                process.Text = process.Text + StringTable.YLPM1s0aCa(196);
        }
    }
}
