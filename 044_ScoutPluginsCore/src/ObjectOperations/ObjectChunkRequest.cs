namespace Scout.Plugins.Core.ObjectOperations
{
    /// <summary>
    /// Запрос списка объектов и общего количества объектов с определенного смещения.
    /// </summary>
    public class ObjectChunkRequest
    {
        /// <summary>
        /// Neither value is range-checked. Negative offsets or counts pass through unchanged.
        /// </summary>
        public ObjectChunkRequest(int offset, int count)
        {
            Offset = offset;
            Count = count;
        }

        public ObjectChunkRequest()
        {
        }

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
