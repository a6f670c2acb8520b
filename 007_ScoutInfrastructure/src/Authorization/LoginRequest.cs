/*
 * Pairs an IP address with user info for a login request; both stay settable after construction.
 */
namespace Scout.Infrastructure.Authorization
{
    public class LoginRequest
    {
        public LoginRequest(string ipAddress, UserInfo userInfo)
        {
            IpAddress = ipAddress;
            UserInfo = userInfo;
        }

        public string IpAddress { get; set; }
        public UserInfo UserInfo { get; set; }
    }
}
