using System.Threading;
using System.Threading.Tasks;

namespace Scout.Plugins.Core.Client.DomainObjectCustomData.View
{
    /// <summary>
    /// Провайдер сохранения пользовательских данных на основе отображений для просмотра и редактирования.
    /// </summary>
    public interface ISavingCustomDataViewProvider : IEditCustomDataViewProvider
    {
        /// <summary>
        /// Асинхронное сохранение.
        /// </summary>
        /// <param name="cancellationToken">Токен отмены операции сохранения.</param>
        /// <returns>Task{SavingCustomDataResult}</returns>
        Task<SavingCustomDataResult> SaveAsync(CancellationToken cancellationToken);
    }
}
