using Scout.Infrastructure.Client.View;
using Scout.Infrastructure.Client;

namespace Scout.Plugins.Core.Client.DomainObjectCustomData.View
{
    /// <summary>
    /// Провайдер отображений для редактирования пользовательских данных.
    /// </summary>
    public interface IEditCustomDataViewProvider : IShowCustomDataViewProvider
    {
        /// <summary>
        /// Получает отображение для редактирования единичного объекта.
        /// </summary>
        /// <param name="customData">Информация о редактируемых пользовательских данных.</param>
        ViewInfo GetViewToEdit(CustomDataResponse customData);

        /// <summary>
        /// Получает пользовательские данные из отображения.
        /// </summary>
        /// <param name="viewModel">ViewModel отображения, заданного в GetViewToEdit или GetViewToMassEdit.</param>
        Plugins.Core.DomainObjectCustomData.ICustomData GetCustomData(ViewModelBase viewModel);

        /// <summary>
        /// Получает отображение для массового редактирования объектов.
        /// </summary>
        /// <param name="customDataCollection">Коллекция информаций о пользовательских данных объектов, подлежащих редактированию.</param>
        ViewInfo GetViewToMassEdit(CustomDataResponse[] customDataCollection);

        /// <summary>
        /// Применяет информацию об изменениях пользовательских данных на коллекцию.
        /// </summary>
        /// <param name="viewModel">ViewModel отображения, заданного в GetViewToEdit или GetViewToMassEdit.</param>
        /// <param name="customDataCollection">Коллекция для применения изменений.</param>
        CustomDataCollection ApplyMassEdit(ViewModelBase viewModel, CustomDataCollection customDataCollection);

        /// <summary>
        /// Определяет, вернёт ли GetCustomData() информацию о времени создания пользовательских данных.
        /// </summary>
        bool IsCreationTimeAvailable { get; }
    }
}
