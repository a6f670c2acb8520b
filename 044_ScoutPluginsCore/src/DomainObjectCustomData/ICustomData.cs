namespace Scout.Plugins.Core.DomainObjectCustomData
{
    /// <summary>
    /// Интерфейс для работы с пользовательскими полями доменного объекта,
    /// текущее значение которых сохраняется в базу данных,
    /// а настройки полей заданы в файлах проекта
    /// </summary>
    public interface ICustomData
    {
        /// <summary>
        /// Создание точной копии пользовательских полей объекта
        /// </summary>
        ICustomData Clone();
    }
}
