namespace Scout.Plugins.Core.Translations
{
    /// <summary>Состояние трансляции</summary>
    public class GatewayTranslationInfo
    {
        /// <summary> Трансляция </summary>
        public GatewayTranslation Translation { get; set; }

        /// <summary>Состояние трансляции</summary>
        public GatewayTranslationState TranslationState { get; set; }

        /// <summary>Описание состояния трансляции</summary>
        public string TranslationStateDescription { get; set; }

        /// <summary>Запущена ли трансляция</summary>
        public bool IsStarted { get; set; }

        /// <summary>Обработанных сообщения</summary>
        public long TranslatedMessagesCount { get; set; }

        /// <summary>Поставленных в очередь сообщений</summary>
        public long EnqueuedMessagesCount { get; set; }
    }
}
