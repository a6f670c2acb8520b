namespace Scout.Plugins.Core.Retranslations
{
    /// <summary>
    /// Состояние одного дублирования на ретрансляторе.
    /// </summary>
    public sealed class RetranslationStatusDto
    {
        /// <summary>
        /// Идентификатор дублирования.
        /// </summary>
        public readonly int RetranslationId;

        /// <summary>
        /// Состояние дублирования.
        /// </summary>
        public readonly RetranslationState State;

        /// <summary>
        /// Описание состояния.
        /// </summary>
        public readonly string Description;

        /// <summary>
        /// Признак того, что дублирование запущено.
        /// </summary>
        public readonly bool IsStarted;

        /// <summary>
        /// Число переданных сообщений.
        /// </summary>
        public readonly ulong RetranslatedMessagesCount;

        /// <summary>
        /// Число сообщений в очереди.
        /// </summary>
        public readonly ulong EnqueuedMessagesCount;

        public RetranslationStatusDto(int retranslationId, RetranslationState state, string description, bool isStarted, ulong retranslatedMessagesCount, ulong enqueuedMessagesCount)
        {
            this.RetranslationId = retranslationId;
            this.State = state;
            this.Description = description;
            this.IsStarted = isStarted;
            this.RetranslatedMessagesCount = retranslatedMessagesCount;
            this.EnqueuedMessagesCount = enqueuedMessagesCount;
        }
    }
}
