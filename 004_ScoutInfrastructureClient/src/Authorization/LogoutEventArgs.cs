using System;

namespace Scout.Infrastructure.Client.Authorization
{
    public class LogoutEventArgs : EventArgs
    {
        public LogoutEventArgs(bool isApplicationClosing)
        {
            IsApplicationClosing = isApplicationClosing;
        }

        /// <summary>
        /// True when the session ends because the application closes; false for a plain logout,
        /// after which the login starts again.
        /// </summary>
        public bool IsApplicationClosing { get; }
    }
}
