using System;

namespace Scout.Infrastructure.Client.Explorer.HingedEquipments
{
    /// <summary>
    /// Контроллер, который позволяет зарегистрировать репозиторий с данными для получения информации о подвешенном оборудовании из модуле с подключенными устройствами
    /// </summary>
    public class HingedEquipmentRepositoryController
    {
        private static readonly Lazy<HingedEquipmentRepositoryController> InstanceFactory;

        /// <summary>
        /// Only one repository can be registered; a new registration replaces the previous one.
        /// </summary>
        private IHingedEquipmentOnlineDataRepository _hingedEquipmentRepository;

        public static HingedEquipmentRepositoryController Instance => InstanceFactory.Value;

        static HingedEquipmentRepositoryController()
        {
            InstanceFactory = new Lazy<HingedEquipmentRepositoryController>(() => new HingedEquipmentRepositoryController(), true);
        }

        private HingedEquipmentRepositoryController() { }

        /// <summary>
        /// Метод для получения зарегистрированного репозитория с данными о подвешенном оборудовании из модуля с подключенными устройствами
        /// </summary>
        /// <returns>Репозиторий для получения информации о подвешенном оборудовании из модуля с подключенными устройствами</returns>
        public IHingedEquipmentOnlineDataRepository GetRepository()
        {
            return _hingedEquipmentRepository;
        }

        /// <summary>
        /// Метод для регистрации репозитория с данными о подвешенном оборудовании
        /// </summary>
        /// <param name="repository">Репозиторий для получения информации о подвешенном оборудовании из модуля с подключенными устройствами</param>
        public void RegisterRepository(IHingedEquipmentOnlineDataRepository repository)
        {
            _hingedEquipmentRepository = repository;
        }

        /// <summary>
        /// Метод для удаления информации о репозитория с данными о подвешенном оборудовании
        /// </summary>
        public void UnregisterRepository()
        {
            // Clears the repository no matter which module registered it.
            _hingedEquipmentRepository = null;
        }
    }
}
