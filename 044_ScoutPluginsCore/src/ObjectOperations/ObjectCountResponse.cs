using System.Runtime.Serialization;

namespace Scout.Plugins.Core.ObjectOperations
{
    /// <summary>
    /// Ответ с общим количеством объекта.
    /// </summary>
    [DataContract]
    public class ObjectCountResponse
    {
        /// <summary>
        /// ErrorText is not set here and stays null.
        /// </summary>
        public ObjectCountResponse(bool result, int count)
        {
            Result = result;
            Count = count;
        }

        public ObjectCountResponse()
        {
        }

        /// <summary>
        /// Общее количество объектов.
        /// </summary>
        [DataMember]
        public int Count { get; set; }
        
        /// <summary>
        /// Результат выполнения операции.
        /// </summary>
        public bool Result { get; set; }

        /// <summary>
        /// Текст ошибки, если операция завершилась неудачно.
        /// </summary>
        public string ErrorText { get; set; }
    }
}
