namespace Scout.Plugins.Core.DriverTokens
{
    /// <summary>
    /// Объект умеющий конвертировать токен из массива байт в строку и наоборот
    /// </summary>
    public interface IDriverTokenConverter
    {
        /// <summary>
        /// Преобразует токен из массива байт в строку (пример: 000435411241 => 0435411241), если у него закодированы специальные данные
        /// Для iButton: отбрасывание 1-го нулевого байта
        /// </summary>
        /// <param name="tokenBytes">Токен в формате массива байт</param>
        /// <param name="tokenString">Токен после конвертации</param>
        /// <returns>Может ли объект умеющий конвертировать токен конвертировать данный токен в строку</returns>
        bool TryConvertToString(byte[] tokenBytes, out string tokenString);

        /// <summary>
        /// Достает специальные данные из строки токена и записывает в массив байт.
        /// Для iButton: Конвертирует симпольную строку в байт-массив длины 6. Инвертирование байтов, если это нужно. Подсчет CRC.
        /// </summary>
        /// <param name="tokenString">Токен в формате строки</param>
        /// <param name="tokenBytes">Токен после конвертации</param>
        /// <returns>Может ли объект умеющий конвертировать токен конвертировать данный из строки в массив байт токен</returns>
        bool TryConvertToByteArray(string tokenString, out byte[] tokenBytes);
    }
}
