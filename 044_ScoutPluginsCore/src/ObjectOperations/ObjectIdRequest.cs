namespace Scout.Plugins.Core.ObjectOperations
{
    /// <summary>
    /// Объект запроса для работы с объектами по их идентификатору.
    /// </summary>
    public class ObjectIdRequest
    {
        /// <summary>
        /// Used by the implicit conversion from int.
        /// </summary>
        public ObjectIdRequest(int objectId)
        {
            Id = objectId;
        }

        public ObjectIdRequest()
        {
        }

        /// <summary>
        /// Идентификатор объекта.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Строковое представление объекта.
        /// </summary>
        /// <returns>Строковое представление объекта.</returns>
        public override string ToString()
        {
            // Gives just the number, so log output shows only the identifier.
            return Id.ToString();
        }

        /// <summary>
        /// Приведение к типу int.
        /// </summary>
        /// <param name="request">Экземпляр объекта.</param>
        public static implicit operator int(ObjectIdRequest request)
        {
            // A null request throws NullReferenceException here, because request.Id is read with
            // no check.
            return request.Id;
        }

        /// <summary>
        /// Приведение к типу <see cref="ObjectIdRequest"/>.
        /// </summary>
        /// <param name="id">Экземпляр объекта.</param>
        public static implicit operator ObjectIdRequest(int id)
        {
            return new ObjectIdRequest(id);
        }
    }
}
