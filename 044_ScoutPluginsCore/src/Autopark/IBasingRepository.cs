/*
 * Defines department labels and a repository contract that lists the available basings and
 * resolves arrays of unit ids by region, by basing, or by department within a basing.
 */
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.Autopark.Data;


namespace Scout.Plugins.Core.Autopark
{
    public enum AutoparkDepartment : byte
    {
        None = 0,
        Use = 1,
        Replacement = 2,
        Sale = 3,
        Reserve = 4
    }
    public interface IBasingsRepository : IRepository
    {
        BasingScopeCollection GetAvailableBasings();
        int[] GetUnitIdsByRegion(int regionId);
        int[] GetUnitIdsByBasing(int basingId);
        /// <summary>
        /// Takes a basing id as well as the department id, so the department is looked up within
        /// that one basing.
        /// </summary>
        int[] GetUnitIdsByDepartment(int basingId, int departmentId);
    }
}
