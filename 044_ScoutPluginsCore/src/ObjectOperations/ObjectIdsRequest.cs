namespace Scout.Plugins.Core.ObjectOperations
{
    /// <summary>
    /// Объект запроса для работы с объектами по их идентификаторам.
    /// </summary>
    public class ObjectIdsRequest
    {
        /// <summary>
        /// The array is stored as given. A null argument leaves Ids null.
        /// </summary>
        public ObjectIdsRequest(int[] ids)
        {
            Ids = ids;
        }

        public ObjectIdsRequest()
        {
            // An empty array, so callers can enumerate Ids without a null check.
            Ids = new int[0];
        }

        /// <summary>
        /// Идентификаторы объекта.
        /// </summary>
        public int[] Ids { get; set; }
    }
}
