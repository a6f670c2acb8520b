/*
 * Holds a per-login logger for each login listed, separated by semicolons, in a text file in the
 * application base directory. Init rebuilds the table once from that file, creating each logger
 * through the controller, and GetSpfLogger looks one up by login. Lookup returns null before Init,
 * for a null login, and for any login not in the file.
 */
using System.Collections.Generic;
using System.IO;

namespace Scout.Platform.Foundation.Components.Diagnostics
{
    public static class LoginExtraLogContainer
    {
        private static readonly string  RootDirectory = $"{System.AppDomain.CurrentDomain.BaseDirectory}";

        public static readonly string ExtraLogFileName = Path.Combine(RootDirectory, "_extralog_logins.txt");
        private static Dictionary<string, ISpfLogger> _loggerByLogin;

        public static int Count { get; private set; }

        /// <summary>
        /// Init clears the table first, but Count is set only at the end, so a missing file or null
        /// controller keeps the previous Count.
        /// </summary>
        public static void Init(SpfSubsystemController controller)
        {
            _loggerByLogin = new Dictionary<string, ISpfLogger>();
            if (!File.Exists(ExtraLogFileName))
            {
                return;
            }

            if (controller == null)
            {
                return;
            }
            
            var logins = File.ReadAllText(ExtraLogFileName)?.Split(';');
            if (logins != null)
                foreach (var trimLogin in logins)
                {
                    if (!string.IsNullOrWhiteSpace(trimLogin))
                    {
                        // Keys are trimmed but lookups are not: file text " x ; y;;" gives keys
                        // "x" and "y", and GetSpfLogger(" x") finds nothing; a repeated login
                        // creates a new logger that replaces the earlier one.
                        var login = trimLogin.Trim();
                        _loggerByLogin[login] = controller.CreateLogger("_extra_log_" + login);
                    }
                }

            Count = _loggerByLogin.Count;
        }

        public static ISpfLogger GetSpfLogger(string login)
        {
            if (login == null)
            {
                return null;
            }
            ISpfLogger result = null;
            _loggerByLogin?.TryGetValue(login, out result);
            return result;
        }
    }
}
