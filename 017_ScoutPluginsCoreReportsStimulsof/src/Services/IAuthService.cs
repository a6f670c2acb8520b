/*
 * Declares one asynchronous method that returns a token string, taking a cancellation token and an
 * optional refresh flag that defaults to false.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Scout.Plugins.Core.Reports.Stimulsoft.Services
{
    public interface IAuthService
    {
        Task<string> GetTokenAsync(CancellationToken cancellationToken, bool refresh = false);
    }
}
