using System;
using Scout.Infrastructure.Client.View;
using Scout.Plugins.Core.DomainObjectCustomData;

namespace Scout.Plugins.Core.Client.DomainObjectCustomData.View
{
    /// <summary>
    /// Провайдер отображений для просмотра пользовательских данных.
    /// </summary>
    public interface IShowCustomDataViewProvider
    {
        /// <summary>
        /// Получает отображение для просмотра.
        /// </summary>
        /// <param name="customDataResponse">Информация о просматриваемых пользовательских данных.</param>
        ViewInfo GetViewToShow(CustomDataResponse customDataResponse);

        /// <summary>
        /// Получает пустые пользовательские данные.
        /// </summary>
        ICustomData GetDefaultCustomData();

        /// <summary>
        /// Получает заголовок секции.
        /// </summary>
        string GetTitle();

        /// <summary>
        /// Получает тип пользовательских данных, с которым работает провайдер.
        /// </summary>
        Guid GetCustomDataType();
    }
}
