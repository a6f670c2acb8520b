/*
 * Plugin that shows the signed-in user's name in the shell. Plug caches the ShellViewModel taken
 * from the application's MainWindow, which must already be a MainWindow instance. Start builds the
 * name from the current session and user. Stop clears navigation, resets the main view and clears
 * the name.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using Scout.Infrastructure;
using Scout.Infrastructure.Authorization;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Manager;
using Scout.Infrastructure.Plugins;
using Scout.Manager;

namespace SessionPlugin
{
    class UserNamePlugin : IPlugin
    {
        private ShellViewModel shellViewModel;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Plug()
        {
            MainWindow window = (MainWindow)Application.Current.MainWindow;
            shellViewModel = window.Model;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnPlug()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Start()
        {
            SessionCookie session = ScoutServerConnection.Instance.CurrentSession;
            if (session == null)
            {
                shellViewModel.UserName = string.Empty;
                return;
            }

            UserInfo user = ScoutServerConnection.Instance.CurrentUser;
            if (user == null || string.IsNullOrEmpty(user.Login))
            {
                shellViewModel.UserName = string.IsNullOrEmpty(session.UserName) ? string.Empty : null;
                return;
            }

            // If the session user name is empty, the result is just user.Login. Otherwise it is
            // session.UserName, then the StringTable.YLPM1s0aCa(0) text, then user.Login.
            var userName = string.IsNullOrEmpty(session.UserName) ? user.Login : session.UserName + StringTable.YLPM1s0aCa(0) + user.Login;
            shellViewModel.UserName = userName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Stop()
        {
            ViewController.Instance.ClearNavigation();
            ViewController.Instance.ShowMainView(null, null);
            shellViewModel.UserName = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ScoutId GetId()
        {
            // The id pairs this class's GUID with the current assembly version, so it changes
            // whenever that version changes.
            return new ScoutId(typeof(UserNamePlugin).GUID, VersionHelper.CurrentAssemblyVersion);
        }
    }
}
