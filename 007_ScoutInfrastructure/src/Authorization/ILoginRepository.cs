/*
 * Declares session calls (sign-in returning a cookie, prolonging a session by id, sign-out) plus
 * update checks and package download keyed by ClientInfo.
 */
using Scout.Infrastructure.Authorization.Updates;
using Scout.Infrastructure.Repositories;

namespace Scout.Infrastructure.Authorization
{
    public interface ILoginRepository : IRepository
    {
        SessionCookie Login(UserInfo user);
        SessionCookie ProlongateSession(UserInfo user, string sessionId);
        void Logout();

        UpdatesInfo CheckUpdates(ClientInfo clientInfo);
        Distributive GetDistributive(ClientInfo clientInfo);
    }
}
