using System.Collections.Generic;

namespace Scout.Plugins.Core.Scopes
{
    /// <summary>
    /// Назначенные для группы водителей области ответственности.
    /// </summary>
    public class AssignedDriverGroupScopesResponse
    {
        /// <summary>
        /// Идентифкатор группы водителей.
        /// </summary>
        public int DriverGroupId { get; set; }

        /// <summary>
        /// Коллекция идентификаторов областей ответственности назначенных для группы водителей.
        /// </summary>
        public ICollection<int> AssignedScopes { get; set; }
    }
}
