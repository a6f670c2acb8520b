/*
 * Returns the desktop commands issued since the point given in the request.
 */
namespace Scout.Plugins.Core.DesktopCommands
{
	public interface IDesktopCommandsRepository : Scout.Infrastructure.Repositories.IRepository
	{
		DesktopCommandsResponse GetCommandsSince(DesktopCommandsRequest request);
	}
}
