/*
 * Repository that sends a recalculation request and returns its response, and reports health as a
 * bool.
 */
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.Client.Manager.Units.RecalculationWizards.Contracts;

namespace Scout.Plugins.Core.Client.Manager.Units.RecalculationWizards.Repositories
{
    public interface IRecalculationRepository : IRepository
    {
        RecalculationResponse Send(RecalculationRequest request);
        bool Health();
    }
}
