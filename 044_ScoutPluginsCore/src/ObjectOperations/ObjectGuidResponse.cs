namespace Scout.Plugins.Core.ObjectOperations
{
    /// <summary>
    /// Объект ответа на запрос о получении объекта по GUID.
    /// </summary>
    public class ObjectGuidResponse
    {
        public ObjectGuidResponse()
        {
        }

        /// <summary>
        /// ErrorText is not set here and stays null.
        /// </summary>
        public ObjectGuidResponse(bool result, System.Guid? id = null)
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
        public System.Guid? Id { get; set; }
    }
}
