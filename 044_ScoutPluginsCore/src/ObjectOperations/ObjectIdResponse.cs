namespace Scout.Plugins.Core.ObjectOperations
{
    /// <summary>
    /// Объект ответа на запрос о получении объекта по идентификатору.
    /// </summary>
    public class ObjectIdResponse
    {
        public ObjectIdResponse()
        {
        }

        /// <summary>
        /// A response that carries no object id, such as a failed operation.
        /// </summary>
        public ObjectIdResponse(bool result)
            : this(result, null)
        {
        }

        /// <summary>
        /// ErrorText is not set here and stays null.
        /// </summary>
        public ObjectIdResponse(bool result, int? id)
        {
            Result = result;
            Id = id;
        }

        /// <summary>
        /// Результат выполнения операции.
        /// </summary>
        public bool Result { get; set; }

        /// <summary>
        /// Текст ошибки, если операция завершилась неудачно.
        /// </summary>
        public string ErrorText { get; set; }

        /// <summary>
        /// Идентификатор объекта.
        /// </summary>
        public int? Id { get; set; }
    }
}
