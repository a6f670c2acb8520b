/*
 * Sends SMS requests over HTTP: the constructor wraps the given connection in a proxy under
 * "smsRest", and SendSms posts through that proxy.
 */
using Scout.Infrastructure.Net.ScoutHttp;

namespace Scout.Plugins.Core.Sms
{
    public class HttpSmsRepository
    {
        private readonly ScoutHttpProxy _proxy;

        public ScoutHttpConnection Connection { get; private set; }
       

        public HttpSmsRepository(ScoutHttpConnection connection)
        {
            Connection = connection;
            _proxy = new ScoutHttpProxy(connection,"smsRest", true);
        }


        public string SendSms(string request)
        {
            // Posts the raw request string to "/SendSms" and returns the proxy's string reply
            // unchanged.
            return _proxy.Post<string, string>(request, "/SendSms");
        }
    }
}
