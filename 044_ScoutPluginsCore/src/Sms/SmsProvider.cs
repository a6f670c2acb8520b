namespace Scout.Plugins.Core.Sms
{
    /// <summary>
    /// Поставщик SMS услуг.
    /// </summary>
    public enum SmsProvider : byte
    {
        /// <summary>
        /// Неизвестный провайдер
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Браузерное API Билайн
        /// </summary>
        Beeline = 1,

        /// <summary>
        /// Браузерное API МТС (Старт)
        /// </summary>
        Mts = 2
    }
}
