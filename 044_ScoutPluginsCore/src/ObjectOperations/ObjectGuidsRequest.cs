namespace Scout.Plugins.Core.ObjectOperations
{
    /// <summary>
    /// Объект запроса для работы с объектами по их GUID.
    /// </summary>
    public class ObjectGuidsRequest
    {
        /// <summary>
        /// The array is stored as given. A null argument leaves Guids null, unlike the
        /// parameterless constructor.
        /// </summary>
        public ObjectGuidsRequest(System.Guid[] guids)
        {
            Guids = guids;
        }

        public ObjectGuidsRequest()
        {
            // An empty array, so callers can enumerate Guids without a null check.
            Guids = new System.Guid[0];
        }

        /// <summary>
        /// Идентификаторы объекта.
        /// </summary>
        public System.Guid[] Guids { get; set; }
    }
}
