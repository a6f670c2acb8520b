using System.Collections.Generic;

namespace Scout.Plugins.Core.Scopes
{
    /// <summary>
    /// Назначенные для групп водителей области ответственности.
    /// </summary>    
    public class DriverGroupsToAssignedScopesResponse
    {
        /// <summary>
        /// Коллекция ответов <see cref="AssignedDriverGroupScopesResponse"/>.
        /// </summary>        
        public ICollection<AssignedDriverGroupScopesResponse> AssignedDriverGroupScopes { get; set; }
    }
}
