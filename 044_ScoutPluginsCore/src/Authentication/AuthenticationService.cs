/*
 * Gets an access token through a password grant. One process-wide instance holds the base URL and
 * client id. GetToken posts a form-encoded request to {baseUrl}/api/auth/token and extracts the
 * access_token value from the reply with a regular expression, returning an empty string
 * otherwise.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Security.Claims;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Scout.Infrastructure;
using Scout.Infrastructure.Helpers;
using System.Net.Http.Headers;

namespace Scout.Plugins.Core.Authentication
{
    public class AuthenticationService
    {
        private static AuthenticationService _instance = null;
        private static object _locker = new object();
        private readonly string _baseUrl;
        private readonly Guid _clientId;

        /// <summary>
        /// Double-checked locking means only the first call creates the instance, so baseUrl and
        /// clientId passed on later calls are ignored.
        /// </summary>
        public static AuthenticationService GetInstance(string baseUrl, Guid clientId)
        {
            if (_instance == null)
            {
                lock (_locker)
                {
                    if (_instance == null)
                    {
                        _instance = new AuthenticationService(baseUrl, clientId);
                    }
                }
            }

            return _instance;
        }

        private AuthenticationService(string baseUrl, Guid clientId)
        {
            _baseUrl = baseUrl;
            _clientId = clientId;
        }

        public async Task<string> GetToken(string username, string password)
        {
            // Null credentials become empty strings before escaping, so they are still sent as
            // empty fields.
            var body = $"grant_type=password&username={Uri.EscapeDataString(username ?? string.Empty)}&password={Uri.EscapeDataString(password ?? string.Empty)}&locale=ru&client_id={_clientId}";
            var accessTokenUrl = $"{_baseUrl}/api/auth/token";

            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, accessTokenUrl);
            request.Content = new StringContent(body, Encoding.UTF8, "application/x-www-form-urlencoded"); //CONTENT-TYPE header

            using (HttpClient client = new HttpClient())
            {
                // Failures thrown by SendAsync are not caught here and reach the caller.
                HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false);

                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK: 
                        var responseText = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                        // Matches "key":value pairs, quoted or not. For
                        // {"access_token":"abc.def","token_type":"bearer"} the Value is abc.def. A
                        // value stops at the first character that is not a word character,
                        // whitespace or one of . \ - / : _ +.
                        Regex r = new Regex("\"(?<Key>[\\w]*)\":\"?(?<Value>([\\s\\w\\d\\.\\\\\\-/:_\\+]+(,[,\\s\\w\\d\\.\\\\\\-/:_\\+]*)?)*)\"?");
                        foreach (Match m in r.Matches(responseText))
                        {
                            if (m.Groups["Key"].Value == "access_token")
                            {
                                return m.Groups["Value"].Value;
                            }
                        }
                        break;
                }
            }

            return string.Empty;
        }
    }
}
