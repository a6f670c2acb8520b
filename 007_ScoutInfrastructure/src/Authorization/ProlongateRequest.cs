/*
 * Bundles user details with the id of a session to prolong.
 */
namespace Scout.Infrastructure.Authorization
{
    public class ProlongateRequest
    {
        public UserInfo UserInfo { get; set; }
        public string SessionId { get; set; }
    }
}
