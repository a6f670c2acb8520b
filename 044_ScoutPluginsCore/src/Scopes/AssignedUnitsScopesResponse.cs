namespace Scout.Plugins.Core.Scopes
{
    /// <summary>
    /// Назначенные для юнитов области ответственности.
    /// </summary>
    public class AssignedUnitsScopesResponse
    {
        /// <summary>
        /// Коллекция идентификаторов назначенных для юнита областей ответственности.
        /// </summary>                
        public AssignedUnitScopes[] AssignedUnitScopes { get; set; }
    }
}
