using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.ObjectOperations;

namespace Scout.Plugins.Core.Drivers
{
    /// <summary>
    /// Sessions can be read by driver or by unit. GetUnitDriverInfo returns only the current driver
    /// on the unit given by its id.
    /// </summary>
    public interface IDriverSessionsRepository : IRepository
    {
        /// <summary>
        /// Получение списка последних сессий водителя
        /// </summary>
        DriverUnitSessionCollection GetDriverSessions(DriverSessionRequest request);

        /// <summary>
        /// Получение списка последних сессий на устройстве
        /// </summary>
        DriverUnitSessionCollection GetUnitSessions(UnitSessionRequest request);

        /// <summary>
        /// Получения информации, о текущем водителю на устройстве
        /// </summary>
        DriverInfo GetUnitDriverInfo(ObjectIdRequest unitId);
    }
}
