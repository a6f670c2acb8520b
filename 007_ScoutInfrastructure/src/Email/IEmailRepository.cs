/*
 * Declares sending one email message with a boolean result.
 */
using Scout.Infrastructure.Repositories;

namespace Scout.Infrastructure.Email
{
    public interface IEmailRepository : IRepository
    {
        bool SendMessage(EmailMessage message);
    }
}
