namespace Scout.Plugins.Core.Scopes
{
    /// <summary>
    /// Назначенные для юнита области ответственности.
    /// </summary>
    public class AssignedUnitScopes
    {
        /// <summary>
        /// Идентифкатор юнита.
        /// </summary>
        public int UnitId { get; set; }
        
        /// <summary>
        /// Коллекция идентификаторов назначенных для юнита областей ответственности.
        /// </summary>
        public int[] AssignedScopes { get; set; }
    }
}
