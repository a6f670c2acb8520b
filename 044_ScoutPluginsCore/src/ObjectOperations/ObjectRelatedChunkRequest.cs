namespace Scout.Plugins.Core.ObjectOperations
{
    /// <summary>
    /// Запрос списка объектов и общего количества объектов с определенного смещения.
    /// </summary>
    public class ObjectRelatedChunkRequest
    {
        public ObjectRelatedChunkRequest(int objectId, ObjectChunkRequest request)
        {
            TargetObjectId = objectId;
            // A null chunk request becomes offset 0 and count 0 rather than an error.
            Offset = request == null ? 0 : request.Offset;
            Count = request == null ? 0 : request.Count;
        }

        public ObjectRelatedChunkRequest(int objectId, int offset, int count)
        {
            TargetObjectId = objectId;
            Offset = offset;
            Count = count;
        }

        public ObjectRelatedChunkRequest()
        {
        }

        /// <summary>
        /// Идентификатор для интересующего объекта.
        /// </summary>
        public int TargetObjectId { get; set; }

        /// <summary>
        /// Смещение.
        /// </summary>
        public int Offset { get; set; }
        
        /// <summary>
        /// Количество объектов для выдачи.
        /// </summary>
        public int Count { get; set; }
    }
}
