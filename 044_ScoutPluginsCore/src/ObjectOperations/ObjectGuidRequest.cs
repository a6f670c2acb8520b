namespace Scout.Plugins.Core.ObjectOperations
{
    /// <summary>
    /// Объект запроса для работы с объектами по их GUID.
    /// </summary>
    public class ObjectGuidRequest
    {
        /// <summary>
        /// Used by the implicit conversion from Guid.
        /// </summary>
        public ObjectGuidRequest(System.Guid guid)
        {
            Guid = guid;
        }

        public ObjectGuidRequest()
        {
        }

        /// <summary>
        /// Идентификатор объекта.
        /// </summary>
        public System.Guid Guid { get; set; }

        /// <summary>
        /// Строковое представление объекта.
        /// </summary>
        /// <returns>Строковое представление объекта.</returns>
        public override string ToString()
        {
            // Gives the bare GUID text, so log output shows only the identifier.
            return Guid.ToString();
        }

        /// <summary>
        /// Приведение к типу guid.
        /// </summary>
        /// <param name="request">Экземпляр объекта.</param>
        public static implicit operator System.Guid(ObjectGuidRequest request)
        {
            // A null request throws NullReferenceException here, because request.Guid is read with
            // no check.
            return request.Guid;
        }

        /// <summary>
        /// Приведение к типу <see cref="ObjectGuidRequest"/>.
        /// </summary>
        /// <param name="id">Экземпляр объекта.</param>
        public static implicit operator ObjectGuidRequest(System.Guid id)
        {
            return new ObjectGuidRequest(id);
        }
    }
}
