/*
 * Repository contract that returns terminal online data for an online-data request.
 */
using Scout.Infrastructure.Repositories;

namespace Scout.Plugins.Core.OnlineData
{
	public interface IOnlineDataRepository :
		IRepository
	{
		TerminalOnlineDataDtoCollection GetOnlineData(OnlineDataRequest request);
	}
}
